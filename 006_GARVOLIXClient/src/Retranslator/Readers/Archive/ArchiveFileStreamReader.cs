/*
 * Starts a server task that relays an archive file from a given time, then reads the stream
 * through the base reader's TCP client; downloads use a client with a large receive buffer
 * instead. The server identifies the relay by this client's IP and _threadId. The speed calls
 * address the same relay by the same pair, so they only make sense after RunTask has started it.
 */
using System;
using System.Net;
using System.Threading;
using GARVOLIX.Client.Retranslator.Clients;
using GARVOLIX.Client.Retranslator.Clients.Tcp;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Retranslator;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.Client.Retranslator.Readers.Archive
{
    /// <summary>
    /// Reads an archive file the server relays from the given position, either for playback or, as
    /// a download, through a client with a large receive buffer.
    /// </summary>
    internal sealed class ArchiveFileStreamReader : BaseStreamReader
    {
        private readonly string _path;
        private readonly DateTime _position;
        private readonly bool _isDownload;

        public ArchiveFileStreamReader(string path, DateTime position, string serverId, bool isDownload)
            : base(serverId)
        {
            // Only the path is checked up front; the position and serverId are taken as given.
            ExceptionHelper.ThrowIfArgumentIsNull(path, "path");

            _path = path;
            _position = position;
            _isDownload = isDownload;
        }

        #region Overrides of BaseStreamReader

        protected override StartRetranslatorResult RunTask()
        {
            return StartFileRetranslatorServerTask.RunSync(_serverId, new MarshalStartFileInfo(_path, _position), ClientParameters.IP, _threadId);
        }

        protected override BaseClientStreamer CreateTcpStreamClient(IPEndPoint ipEndPoint, CancellationToken cancellationToken)
        {
            return _isDownload
                       ? new TcpStreamClientWithLargeRecieveBuffer(ipEndPoint, cancellationToken)
                       : base.CreateTcpStreamClient(ipEndPoint, cancellationToken);
        }

        public override void IncreaseSpeed()
        {
            // The server holder resolves _serverId to its server on each call, so speed changes go
            // to the server that runs the relay.
            ProcessManager.GetRetranslatorFacade(ServerHolder.Instance.Get(_serverId)).IncreaseSpeed(ClientParameters.IP, _threadId);
        }

        public override void DecreaseSpeed()
        {
            ProcessManager.GetRetranslatorFacade(ServerHolder.Instance.Get(_serverId)).DecreaseSpeed(ClientParameters.IP, _threadId);
        }

        #endregion
    }
}
