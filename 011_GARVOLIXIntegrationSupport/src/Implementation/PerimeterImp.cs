/*
 * Answers integration requests about server endpoints and about the devices and channels a session
 * may see. GetServerList gathers the integration endpoint of each active satellite that is not the
 * current server and that has an integration node, then adds two endpoints, net.tcp and http, from
 * the current server's own configuration. GetPerimeter builds one Device per system device, filled
 * with the channels the session is allowed to see. Each channel carries its PTZ capability from
 * the vendor factory, its streams, its guard state and its recording state. In both public methods
 * any failure is logged under the session and replaced by PerimeterNotFoundedException.
 */
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationInterface.XmlSchemas.Perimeter;
using GARVOLIX.IntegrationSupport.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Nodes.Nodes;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.TaskServer.Domains.Factory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.IntegrationSupport.Implementation
{
  public class PerimeterImp : ImplementationBase
  {
    /// <summary>
    /// Result order is the satellites in the holder's enumeration order, then the current server's
    /// net.tcp entry, then its http entry.
    /// </summary>
    public ServerListOut GetServerList(ServerListIn documentIn, ServerListOut documentOut)
    {
      try
      {
        var servers = new List<Server>();

        // Each active satellite contributes its integration endpoint. Satellites without an
        // integration node are skipped rather than treated as errors.
        // The current server stands in the holder too; it is listed below from its own configuration.
        var serverActives = ServerHolder.Instance.GetActiveSatellites().Values
          .Where(s => s.ServerId != ServerNodeParameters.Instance.CurrentServer.ServerId).ToList();
        foreach (var serverActive in serverActives)
        {
          // A null integration node only skips that satellite, but an exception thrown here fails
          // the whole list.
          var conf = ServerNodeManager.GetServerNetwork(serverActive).GetIntegrationNode();

          if (conf == null)
            continue;

          servers.Add(CreateServer(conf));
        }

        // The argument is a MarshalConfigIntegration, so the overload returning two servers is
        // chosen here rather than the single-server one.
        servers.AddRange(CreateServer(ServerNodeParameters.Instance.CurrentServer.ConfigIntegration));

        // ServerList is assigned only after every endpoint is built, so a failure part way leaves
        // the document unchanged.
        documentOut.ServerList = servers;

      }
      catch (Exception e)
      {
        _loggerHelper.WriteLog(documentIn.Header.Session, e.Message);
        // The original message reaches only the log keyed by session; the caller gets a generic
        // exception with no detail.
        throw new PerimeterNotFoundedException();
      }

      return documentOut;
    }

    /// <summary>
    /// Hands back documentOut exactly as received, with no state read or changed.
    /// </summary>
    public ServerPollOut ServerPoll(ServerPollIn documentIn, ServerPollOut documentOut)
    {
      return documentOut;
    }

    //Get: Device, Channel
    public PerimeterOut GetPerimeter(PerimeterIn documentIn, PerimeterOut documentOut)
    {
      try
      {
        // A failure in any single device or channel aborts the whole perimeter, for example an
        // unknown stream type or a failed PTZ query.
        documentOut.Devices = GetDevices(documentIn.Header.Session);
      }
      catch (Exception e)
      {
        _loggerHelper.WriteLog(documentIn.Header.Session, e.Message);
        throw new PerimeterNotFoundedException();
      }
      return documentOut;
    }

    #region private methods

    private List<Device> GetDevices(Guid sessionGuid)
    {
      // The query is lazy; CreateDevice runs only when AddRange enumerates it, and devices
      // returned as null are filtered out.
      var receivedDevices =
        IoCServiceHelper.SystemPerimeter.GetDevices()
          .Select(device => CreateDevice(device, sessionGuid))
          .Where(deviceItem=> deviceItem != null);

      var devices = new List<Device>();
      devices.AddRange(receivedDevices);

      return devices;
    }

    private Server CreateServer(MarshalIntegrationData data)
    {
      Server server = new Server
      {
        Protocol = WCFAutomationHelper.GetProtocol(data.Protocol),
        IP = data.IP,
        Port = data.Port,
        Url = string.Format("{0}://{1}:{2}/{3}", WCFAutomationHelper.GetProtocol(data.Protocol), data.IP, data.Port, "Integration")
      };

      return server;
    }

    private IEnumerable<Server> CreateServer(MarshalConfigIntegration data)
    {
      // Protocol strings are fixed, and each entry takes its own IP and port pair from the
      // configuration.
      var servers = new List<Server>
      {
        new Server
        {
          // Данные сервера интеграции
          Protocol = "net.tcp",
          IP = data.TcpIp,
          Port = data.TcpPort,
          Url = string.Format("{0}://{1}:{2}/{3}", "net.tcp", data.TcpIp, data.TcpPort, "Integration")
        },
        new Server
        {
          // Данные сервера интеграции
          Protocol = "http",
          IP = data.HttpIp,
          Port = data.HttpPort,
          Url = string.Format("{0}://{1}:{2}/{3}", "http", data.HttpIp, data.HttpPort, "Integration")
        }
      };

      return servers;
    }

    /// <summary>
    /// isDelete is never passed by GetDevices, so devices from the perimeter always have IsDeleted
    /// false.
    /// </summary>
    private Device CreateDevice(MarshalDevice device, Guid sessionGuid, bool isDelete = false)
    {
      var result = new Device
      {
        Guid = device.Guid,
        Ip = device.Ip,
        IsDeleted = isDelete,
        Name = device.Name,
        Status = device.Status.ConvertTo(),
        Vendor = device.Vendor.Id,
        IsRtspVideo = device.RtspEnabled
      };

      // The initializer has already set result.Status, which GetChannels copies into each
      // channel's Status.
      result.Channels = GetChannels(device, result, sessionGuid);


      // A device with no channels, or with every channel hidden from this session, returns null
      // and is dropped by GetDevices.
      if (result.Channels.Count == 0) return null;


      return result;
    }

    private List<GARVOLIX.IntegrationInterface.Channel> GetChannels(MarshalDevice device, Device itemDevice, Guid sessionGuid)
    {
      // The factory is resolved once per device and reused for each channel's PTZ query.
      var factory = IoCServiceServer.Instance.Get<IVendorFactory>();

      var channels = new List<GARVOLIX.IntegrationInterface.Channel>();

      foreach (MarshalChannel item in device.Channels)
      {
        // Channels the session may not see are skipped before the PTZ query, so they cost no
        // vendor call.
        if (!IsAllowChannel(sessionGuid, item.Guid))
          continue;

        var ptzInformationInfo = device.ToPtzInformationInfo(item.ChannelNumber);
        // .Result blocks on each query in turn, so building the perimeter takes longer as the
        // number of allowed channels grows.
        var ptzInformationResult = factory.GetPtzInformationAsync(device.VendorId, ptzInformationInfo, null, null).Result;

        var channel = new GARVOLIX.IntegrationInterface.Channel
        {
          Name = item.Name,
          Number = item.ChannelNumber,
          Guid = item.Guid,
          Status = itemDevice.Status,
          CumulativeStatus = device.Status == MarshalDeviceStatuses.NotAvailable ? CumulativeStatus.Problem : CumulativeStatus.Normal,
          IsPtz = ptzInformationResult.ExecuteResult.IsSuccess && ptzInformationResult.PtzResult.IsEnable,
          CountPresets = item.MaxPresetNum,
          CountTemplateBypass = item.MaxTourNum,
          Streams = GetStreams(item),
          Vendor = item.CoupledDevice.Vendor.Id,
          IsOnGuard = GetIsOnGuard(item),
          IsRecordOnline = GetIsRecordOnline(item)
        };

        channels.Add(channel);
      }

      return channels;
    }

    private List<Stream> GetStreams(MarshalChannel channel)
    {
      var streams = new List<Stream>();

      foreach (MarshalStream item in channel.Streams)
      {
        int streamNumber;
        // Maps stream types to numbers 0 to 3 in order: MainStream 0, ExtraStream1 1,
        // ExtraStream2 2, ExtraStream3 3.
        switch (item.Type)
        {
          case MarshalStreamTypes.MainStream:
            streamNumber = 00;
            break;
          case MarshalStreamTypes.ExtraStream1:
            streamNumber = 01;
            break;
          case MarshalStreamTypes.ExtraStream2:
            streamNumber = 02;
            break;
          case MarshalStreamTypes.ExtraStream3:
            streamNumber = 03;
            break;
          default:
            // An unrecognised stream type throws, and the exception travels up to GetPerimeter's
            // catch.
            throw new ArgumentOutOfRangeException();
        }


        var paramsAddress = item.RtspLink;

        var iStream = new Stream
        {
          Number = streamNumber,
          Rtsp = paramsAddress ?? string.Empty

        };

        streams.Add(iStream);

      }

      return streams;
    }

    private bool GetIsOnGuard(MarshalChannel channel)
    {
      // Guard state is read per channel by GUID from the alarm rule facade.
      return IoCServiceHelper.AlarmRuleFacade.IsSecurityOnGuard(channel.Guid);
    }

    private bool GetIsRecordOnline(MarshalChannel channel)
    {
      var recordTypes = IoCServiceHelper.ArchiveManager.GetRecordingTypes(channel.Guid);

      // Recording counts as online if the channel records with any type. An empty list gives
      // false.
      return recordTypes.Any();
    }

    #endregion
  }
}
