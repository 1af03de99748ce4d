using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskClient.Perimeters;

namespace GARVOLIX.Client.Retranslator.Readers.Online.Observers
{
    /// <summary>
    /// What watches an online stream (a surveillance cell): it is told the stream's status and is
    /// known to the reader factory by its identificator.
    /// </summary>
    public interface IStreamObserver
    {
        Guid GetIdentificator { get; }

        void SendStatus(Guid channel, MarshalStreamTypes type, StreamStatus status);
    }
}
