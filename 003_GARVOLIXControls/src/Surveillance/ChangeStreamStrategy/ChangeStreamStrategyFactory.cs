/*
 * Chooses how to switch a surveillance cell to a new stream type. It counts retranslator readers
 * on the channel for the old and the new type under the controller's identifier. When both counts
 * are zero or the coupled device has RTSP enabled, the existing source is changed in place;
 * otherwise a new source is built by NewMediaSourceStrategy.
 */
using System;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.Client.Retranslator.Readers.Online.Observers;
using GARVOLIX.Client.Retranslator;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MediaSource.MediaSources;


namespace GARVOLIX.Controls.Surveillance.ChangeStreamStrategy
{
    public class ChangeStreamStrategyFactory
    {
        public static IChangeStreamStrategy Create(ISurveillanceCellController controller, IMediaSource mediaSource, IntPtr handle,
            MarshalStreamTypes oldStreamType, MarshalStreamTypes newStreamType)
        {
            var videoChannel = controller.Channel;
            // The controller must also be an IStreamObserver, or this cast throws.
            var identificator = ((IStreamObserver) controller).GetIdentificator;
            var streamDataReadersCount = RetranslatorReaderFactory.GetCountReader(videoChannel.Guid, oldStreamType, identificator);
            var videoHeaderReadersCount = RetranslatorReaderFactory.GetCountReader(videoChannel.Guid, newStreamType, identificator);

            // Example: old-type count 2, new-type count 0, RTSP off gives NewMediaSourceStrategy;
            // counts 0 and 0, or any counts with RTSP on, give ChangeMediaSourceStrategy.
            if ((streamDataReadersCount == 0 && videoHeaderReadersCount == 0) || videoChannel.CoupledDevice.RtspEnabled)
            {
                return new ChangeMediaSourceStrategy(mediaSource, controller, newStreamType);
            }

            return new NewMediaSourceStrategy(mediaSource, controller, newStreamType, handle);
        }
    }
}
