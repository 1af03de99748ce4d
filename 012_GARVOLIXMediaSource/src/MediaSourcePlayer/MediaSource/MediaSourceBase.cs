/*
 * Abstract base for media players behind the IMediaSource contract: subclasses supply opening,
 * playback, seeking, frame stepping, speed and volume control, snapshots and stream metadata. The
 * base holds shared protected state that subclasses read and update, namely position, speed ratio,
 * volume, sound flag, stream info, output frame size and the last frame bitmap. It also owns the
 * events, which subclasses fire through the protected Raise methods after they change state.
 * Status can be read publicly but set only by subclasses, and Resume and Refresh do nothing unless
 * overridden.
 */
using System;

namespace MediaSourcePlayer.MediaSource
{
    public abstract class MediaSourceBase : GARVOLIX.MediaSource.MediaSources.IMediaSource, System.IDisposable
    {
        protected TimeSpan _position = new TimeSpan(0);
        /// <summary>
        /// Starts at 1 with position zero, while volume stays 0 and sound stays off until a
        /// subclass sets them.
        /// </summary>
        protected double _speedRatio = 1;
        protected double _volume = 0;
        protected bool _isSoundEnabled = false;
        /// <summary>
        /// Placeholder of zero sizes and rates with no-bitrate and unknown codec and container
        /// values, held until a subclass loads real stream data. A subclass that replaces it can
        /// tell listeners through RaiseStreamInfoCahnged.
        /// </summary>
        protected GARVOLIX.NativePlayerWrap.StreamInfo StreamInfo = new GARVOLIX.NativePlayerWrap.StreamInfo(0, 0, 0, GARVOLIX.NativePlayerWrap.BitrateType.NoBitrate, GARVOLIX.NativePlayerWrap.CodecType.UnknownCodec, GARVOLIX.NativePlayerWrap.ContainerType.UnknownContainerType, false, false, 0, 0);
        protected GARVOLIX.NativePlayerWrap.FrameSize _outFrameSize = new GARVOLIX.NativePlayerWrap.FrameSize(0, 0);
        /// <summary>
        /// Stays null until a subclass stores a decoded frame, so readers must handle null.
        /// </summary>
        protected System.Windows.Media.Imaging.WriteableBitmap _lastFrame = null;
        /// <summary>
        /// Holds the enum's default value until a subclass assigns Status.
        /// </summary>
        private GARVOLIX.MediaSource.MediaSources.MediaSourceStatus _status;

        public abstract TimeSpan NaturalDuration { get; }
        public abstract TimeSpan Position { get; }
        public abstract int Fps { get; }
        public abstract void SetPosition(uint position);

        public abstract GARVOLIX.NativePlayerWrap.FrameSize OriginalFrameSize { get; }
        public abstract uint Bitrate { get; }
        public abstract GARVOLIX.NativePlayerWrap.BitrateType BitrateType { get; }
        public abstract GARVOLIX.NativePlayerWrap.CodecType CodecType { get; }
        public abstract GARVOLIX.NativePlayerWrap.ContainerType ContainerType { get; }
        public abstract bool HasVideo { get; }
        public abstract bool HasAudio { get; }

        public abstract double SpeedRatio { get; set; }
        public abstract double Volume { get; set; }
        public abstract bool IsSoundEnabled { get; set; }

        public abstract void Open(IntPtr wndHandle);
        public abstract void Play();
        public abstract void ShowNextFrame();
        public abstract void ShowPrevFrame();
        public abstract bool IncreasePlaybackSpeed();
        public abstract bool DecreasePlaybackSpeed();
        public abstract void Pause();
        public abstract void Stop();
        public abstract void Close();
        public abstract void SaveSnapshoot(string directoryPath, string fileName);
        /// <summary>
        /// Dispose is abstract, so each subclass alone decides what to release.
        /// </summary>
        public abstract void Dispose();
        public virtual void Resume() { }
        public virtual void Refresh() { }

        /// <summary>
        /// Assigning Status does not fire StateChanged by itself; a subclass must call
        /// RaiseStateChanged after it changes status.
        /// </summary>
        public virtual GARVOLIX.MediaSource.MediaSources.MediaSourceStatus Status
        {
            get => _status;
            protected set => _status = value;
        }

        public event System.EventHandler StateChanged;
        public event System.EventHandler PositionChanged;
        public event System.EventHandler StreamInfoCahnged;
        protected virtual void RaiseStreamInfoCahnged()
        {
            // Copying the delegate to a local first means that an unsubscribe between the null
            // check and the call cannot cause a NullReferenceException. Every Raise method below
            // does the same.
            var handler = StreamInfoCahnged;
            if (handler != null) handler(this, System.EventArgs.Empty);
        }

        public event System.EventHandler MediaEnded;
        public event System.EventHandler MediaOpened;
        public event System.EventHandler OnStopTranslator;

        private bool _isOriginalAspectRatio;
        /// <summary>
        /// The base only stores this flag and applies no aspect logic, so any effect on rendering
        /// must come from an override.
        /// </summary>
        public virtual bool IsOriginalAspectRatio
        {
            get => _isOriginalAspectRatio;
            set => _isOriginalAspectRatio = value;
        }

        protected void RaiseStateChanged() {
            var handler = StateChanged;
            if (handler != null) handler(this, System.EventArgs.Empty);
        }
        protected void RaisePositionChanged() {
            var handler = PositionChanged;
            if (handler != null) handler(this, System.EventArgs.Empty);
        }
        protected void RaiseMediaEnded() {
            var handler = MediaEnded;
            if (handler != null) handler(this, System.EventArgs.Empty);
        }
        protected void RaiseMediaOpened() {
            var handler = MediaOpened;
            if (handler != null) handler(this, System.EventArgs.Empty);
        }
        /// <summary>
        /// Fires OnStopTranslator with empty arguments and, like the other Raise methods, does
        /// nothing when there are no subscribers.
        /// </summary>
        protected void RaiseOnStopTranslator() {
            var handler = OnStopTranslator;
            if (handler != null) {
                handler(this, System.EventArgs.Empty);
            }
        }
    }
}
