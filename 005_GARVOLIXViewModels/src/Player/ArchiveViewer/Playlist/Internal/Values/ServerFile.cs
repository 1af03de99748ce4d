/*
 * A playlist entry that needs no local copy, so LoadFromServerAsync does nothing. Status asks
 * clFile.IsExist once and caches the answer in _status. The two-argument constructor presets that
 * cache to Fake, which makes IsFake true and skips the existence check.
 */
using System;

using GARVOLIX.Client.Configs;
using GARVOLIX.Client.FileSystemBrowser.Server;
using GARVOLIX.MediaSource.PlayList;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.Values
{
    public class ServerFile : BasePlayListValue
    {
        private PlayListFileStatus? _status;

        public override PlayListFileStatus Status
        {
            get
            {
                // The answer is cached after the first read, so later changes on the server are
                // not reflected.
                if (!_status.HasValue)
                {
                    _status = clFile.IsExist(Server, PathOnServer) ? PlayListFileStatus.Exist : PlayListFileStatus.NotFound;
                }

                return _status.Value;
            }
        }

        public override bool IsFake
        {
            get { return _status == PlayListFileStatus.Fake; }
        }

        public ServerFile(string pathOnServer, clConfigServer server,
                          DateTime startTime, DateTime endTime)
            : base(pathOnServer, server, startTime, endTime)
        {
        }

        public ServerFile(DateTime startTime, DateTime endTime)
            : base(null, null, startTime, endTime)
        {
            // With no path or server, presetting _status keeps Status from calling clFile.IsExist
            // with null arguments.
            _status = PlayListFileStatus.Fake;
        }

        public override void LoadFromServerAsync()
        {
            
        }
    }
}
