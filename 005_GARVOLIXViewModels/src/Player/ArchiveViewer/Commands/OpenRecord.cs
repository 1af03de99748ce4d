/*
 * Viewer command carrying a channel plus a start time, and the start time cannot change after
 * construction.
 */
using System;
using GARVOLIX.Client.Device;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Commands
{
    public class OpenRecord : BaseOpenCommand
    {
        public OpenRecord(clChannel channel, DateTime start) : base(channel)
        {
            Start = start;
        }

        public DateTime Start { get; private set; }
    }
}
