/*
 * A channel offered for export, with a selection flag and an event raised when the selection
 * changes.
 */
using System;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.DownloadArchive
{
    public interface IChannelExportVm
    {
        event EventHandler OnSelectedChanged;

        clChannel Channel { get; }
        bool IsSelected { get; set; }
    }
}
