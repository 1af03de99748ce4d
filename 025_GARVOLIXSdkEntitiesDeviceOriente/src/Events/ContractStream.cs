/*
 * Code Contracts class bound to IStream through ContractClassFor; the contract tools apply its
 * Requires and Ensures to each IStream implementation, and the default returns only let the bodies
 * compile. Only two members have bodies with conditions, and all the others stay abstract and
 * unchecked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.SdkEntities.DeviceOriented;

namespace GARVOLIX.SdkEntities.Events
{
    /// <summary>
    /// Contract checks of <see cref="IStream"/>: a stream always belongs to a channel, and a query
    /// of record files takes an interval whose start is not after its end and returns a list.
    /// Members without a check stay abstract.
    /// </summary>
    [ContractClassFor(typeof(IStream))]
    internal abstract class ContractStream : IStream
    {
        public Channel CoupledChannel
        {
            get
            {
                // A stream must always report its channel; an implementation returning null breaks
                // the postcondition.
                Contract.Ensures(Contract.Result<Channel>() != null);
                return default(Channel);
            }
        }

        public List<FilePlayer> QueryRecordFiles(DateTime timeStart, DateTime timeEnd)
        {
            // Equal times are allowed, e.g. 10:00 to 10:00, while a start of 10:05 with an end of
            // 10:00 breaks the precondition before the implementation runs.
            Contract.Requires(timeStart <= timeEnd);
            // With no recordings in the interval, an implementation must return an empty list
            // rather than null.
            Contract.Ensures(Contract.Result<List<FilePlayer>>() != null);
            return default(List<FilePlayer>);
        }

        /// <summary>
        /// The abstract members carry no conditions.
        /// </summary>
        public abstract event EventHandler<FrameDataEventArgs> NewFrameData;
        public abstract byte[] InitBytes { get; }
        public abstract bool AudioIsEnabled { get; set; }
        public abstract ImageSize ImageSize { get; set; }
        public abstract IEnumerable<ImageSize> SupportedImageSizes { get; }
        public abstract MarshalEncodeModes EncodeMode { get; set; }
        public abstract AudioEncodeModes AudioEncodeMode { get; set; }
        public abstract IEnumerable<MarshalEncodeModes> SupportedEncodeModes { get; }
        public abstract int BitRate { get; set; }
        public abstract byte FrameRate { get; set; }
        public abstract byte KeyFrameInterval { get; set; }
        public abstract BitRateTypes BitRateType { get; set; }
        public abstract StreamTypes StreamType { get; }
        public abstract StreamStatuses Status { get; }
        public abstract int DeviceVendorType { get; }
        public abstract void AddPlayHandle(IntPtr hWnd);
        public abstract void RemovePlayHandle(IntPtr hWnd);
        public abstract void RealPlayPause(bool pause);
        public abstract void StartRecord();
        public abstract void StopRecord();
        public abstract event EventHandler<StreamStatusChangedEventArgs> StreamStatusChanged;
        public abstract void AbortGettingFrameData();
        public abstract void RestartGettingFrameData();
        public abstract event EventHandler OnStopTranslator;
        public abstract void IncreaseSpeed();
        public abstract void DecreaseSpeed();
    }
}
