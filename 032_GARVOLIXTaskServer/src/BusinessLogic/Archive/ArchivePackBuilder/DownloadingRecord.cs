/*
 * Runs one archive export for a channel and time range into a file. Execute looks up the channel
 * and its coupled device, asks the vendor factory to start the export, passes this object as the
 * observer and blocks until the start call returns. The export reports back through
 * ProgressReceive, which checks the parent and own cancellation sources, calls Stop on
 * cancellation and forwards the percentage to OnDownloadProgress. Stop cancels the private token
 * source that was given to the vendor call.
 */
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords.Observers;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.ArhiveEventArgs;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Domains.Factory;
using System;
using System.Threading;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
    public class DownloadingRecord : MarshalByRefObject, IExportRecordStreamObserver
    {

        private readonly Guid _channelGuid;


        private readonly DateTime _dateStart;
        private readonly DateTime _dateEnd;
        private readonly string _filePath;
        /// <summary>
        /// May be null, which Stop and ProgressReceive check; it is only read here, while the
        /// private source below is created per instance and is the one handed to the vendor export.
        /// </summary>
        private readonly CancellationTokenSource _parentCancellationTokenSource;
        private readonly CancellationTokenSource _cancellationTokenSource;
        #region Observers
        /// <summary>
        /// A public delegate field rather than an event, so holders can replace it; ProgressReceive
        /// invokes it only when it is not null.
        /// </summary>
        public EventHandler<DownloadProgressUpdatedEventArgs> OnDownloadProgress;
        #endregion
        public DownloadingRecord(Guid channelGuid, DateTime dateStart, DateTime dateEnd, string filePath, CancellationTokenSource parentCancellationTokenSource)
        {
            _channelGuid = channelGuid;
            _dateStart = dateStart;
            _dateEnd = dateEnd;
            _filePath = filePath;
            _parentCancellationTokenSource = parentCancellationTokenSource;
            _cancellationTokenSource = new CancellationTokenSource();
        }

        public bool Execute()
        {
            var systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
            MarshalChannel channel = systemPerimeter.GetChannel(_channelGuid);
            MarshalDevice device = channel.CoupledDevice;

            var vendorFactory = IoCServiceServer.Instance.Get<IVendorFactory>();
            StartDeviceExportRecordInfo startDeviceExportRecordInfo = device.ToStartDeviceExportRecordInfo(_filePath, channel.ChannelNumber, _dateStart, _dateEnd);
            // .Result blocks the calling thread until the start task finishes, and a fault in that
            // task surfaces wrapped in an AggregateException.
            var result = vendorFactory.DeviceExportRecordStartAsync(device.VendorId, startDeviceExportRecordInfo, this, _cancellationTokenSource).Result;

            return result.ExecuteResult.IsSuccess;
        }

        public void Stop()
        {
            // Both branches act only while the own source is not yet cancelled, so after the first
            // cancellation a repeated Stop call does nothing; this branch handles a cancelled
            // parent and the next one any other caller.
            if (_parentCancellationTokenSource!=null && _parentCancellationTokenSource.IsCancellationRequested && !_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
                _cancellationTokenSource.Dispose();
            }
            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
                _cancellationTokenSource.Dispose();
            }
        }
        public void ReceiveNewFrame(byte[] buffer)
        {
            
        }

        public void ProgressReceive(uint progress)
        {
            // A cancellation exception from either check only triggers Stop; the percentage is
            // still forwarded to subscribers below in both cases.
            try
            {
                if (_parentCancellationTokenSource != null)
                {
                    ExceptionHelper.ThrowIfCancellationRequested(_parentCancellationTokenSource, "");
                }

                if (_cancellationTokenSource != null)
                {
                    ExceptionHelper.ThrowIfCancellationRequested(_cancellationTokenSource, "");
                }
            }
            catch (OperationCanceledException)
            {
                Stop();
            }

            if (OnDownloadProgress != null)
                OnDownloadProgress(this, new DownloadProgressUpdatedEventArgs(progress));
        }

        public void DownloadCompleted()
        {
            
        }
    }
}
